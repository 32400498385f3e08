/*
 * Handles the command that removes an implement, and refuses when the implement is missing or
 * still referenced. Handle restores the aggregate from RepositorioImplemento and asks the Bus for
 * the sum of references to it through CalcularReferenciasImplemento. It removes the implement
 * inside a unit of work only when that sum is not above zero. Each outcome, refusal or success,
 * comes back as a single event and is not thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Dados;
using Solribex.Dominio.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Dominio.Aplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
  internal sealed class CasoUsoDescadastrarImplemento : CommandHandler<DescadastrarImplemento>
  {
    private readonly Bus bus;
    private readonly RepositorioImplemento repositorioImplemento;
    private readonly UnitOfWorkFactory unitOfWorkFactory;
    public CasoUsoDescadastrarImplemento(Bus bus, RepositorioImplemento repositorioImplemento, UnitOfWorkFactory unitOfWorkFactory)
    {
      this.bus = bus;
      this.repositorioImplemento = repositorioImplemento;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }
    public async Task<IEnumerable<EventMessage>> Handle(DescadastrarImplemento request, CancellationToken cancellationToken)
    {
      IdentidadeImplemento identidade = new IdentidadeImplemento(request.Identidade);
      Implemento implemento = await repositorioImplemento.Restaurar(identidade, cancellationToken).NoSync();
      // A missing implement ends the request here, before any reference lookup is sent over the
      // bus.
      if (implemento == null)
        return Resultado.Evento(new ImplementoNaoEncontrado(request.Identidade));
      SomaReferenciasImplemento referenciasImplemento = await CalcularReferenciasImplemento(identidade, cancellationToken).NoSync();
      // Any positive total blocks removal: a Total of 2 returns the refusal event and nothing is
      // deleted. The check runs before the unit of work is created, so a refused request opens
      // none.
      if (referenciasImplemento.Total > 0)
        return Resultado.Evento(new NaoPermitidoDescadastrarImplementoComSubordinados(identidade.Valor));
      using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();
        await repositorioImplemento.Remover(implemento, unitOfWork.Context).NoSync();
        // Commit is reached only if Begin and Remover finish without throwing, and the using block
        // disposes the unit of work in either case.
        unitOfWork.Commit();
      }
      return Resultado.Evento(new ImplementoDescadastrado(request.Identidade));
    }
    /// <summary>
    /// The count comes from whatever handles ObterSomaReferenciasImplemento on the bus, which
    /// receives the raw identity value.
    /// </summary>
    private Task<SomaReferenciasImplemento> CalcularReferenciasImplemento(IdentidadeImplemento identidade, CancellationToken cancellationToken)
    {
      return bus.Send(new ObterSomaReferenciasImplemento(identidade.Valor), cancellationToken);
    }
  }
}
