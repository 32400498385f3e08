/*
 * Handles the command that moves an implement to a different company. Handle first checks that the
 * implement exists and then that the target company exists, and each failure returns its own
 * not-found event. It then lets the Implemento aggregate apply the change. The events the
 * aggregate returns decide whether anything is stored: a no-change result ends the request with no
 * event, and otherwise the aggregate is saved through RepositorioImplemento inside a unit of work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Dados;
using Solribex.Dominio.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Dominio.Aplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
  internal sealed class CasoUsoReassociarEmpresaImplemento : CommandHandler<ReassociarEmpresaImplemento>
  {
    private readonly RepositorioEmpresa repositorioEmpresa;
    private readonly RepositorioImplemento repositorioImplemento;
    private readonly UnitOfWorkFactory unitOfWorkFactory;
    public CasoUsoReassociarEmpresaImplemento(RepositorioEmpresa repositorioEmpresa, RepositorioImplemento repositorioImplemento, UnitOfWorkFactory unitOfWorkFactory)
    {
      this.repositorioEmpresa = repositorioEmpresa;
      this.repositorioImplemento = repositorioImplemento;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }
    public async Task<IEnumerable<EventMessage>> Handle(ReassociarEmpresaImplemento request, CancellationToken cancellationToken)
    {
      Implemento implemento = await repositorioImplemento.Restaurar(new IdentidadeImplemento(request.Identidade), cancellationToken).NoSync();
      if (implemento == null)
        return Resultado.Evento(new ImplementoNaoEncontrado(request.Identidade));
      IdentidadeEmpresa empresa = new IdentidadeEmpresa(request.NovaEmpresa);
      // Only existence is checked here, and the company aggregate is not loaded. Because the
      // implement was restored first, an unknown implement is reported before an unknown company.
      bool empresaExiste = await repositorioEmpresa.Existe(empresa, cancellationToken).NoSync();
      if (!empresaExiste)
        return Resultado.Evento(new EmpresaNaoEncontrada(request.NovaEmpresa));
      DomainEventCollection eventos = implemento.ReassociarEmpresa(empresa);
      // When the aggregate reports NenhumaAlteracaoFoiRealizada, the handler returns no event and
      // never opens a unit of work, so nothing is saved.
      if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
        return Resultado.NenhumEvento;
      using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();
        await repositorioImplemento.Salvar(implemento, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
      }
      // The success event is built from the request's values, not from the events the aggregate
      // returned.
      return Resultado.Evento(new EmpresaImplementoReassociada(request.Identidade, request.NovaEmpresa));
    }
  }
}
