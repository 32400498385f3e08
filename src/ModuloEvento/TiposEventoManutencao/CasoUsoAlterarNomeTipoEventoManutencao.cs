/*
 * Renames a maintenance event type. The handler restores the aggregate by the request's identity
 * and applies the new name to it. It persists the aggregate only when the aggregate reports a
 * change and no stored type already holds that name. Each outcome is returned as event messages
 * rather than thrown: not found, an empty result for no change, duplicate name, or renamed. The
 * save runs inside a unit of work that is begun before the repository call and committed after it.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoManutencao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Eventos;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable SA1600 // Elementos devem ser documentados
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoManutencao
{
  internal sealed class CasoUsoAlterarNomeTipoEventoManutencao :
    CommandHandler<AlterarNomeTipoEventoManutencao>
  {
    private readonly RepositorioTipoEventoManutencao repositorioTipoEventoManutencao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoAlterarNomeTipoEventoManutencao(
      RepositorioTipoEventoManutencao repositorioTipoEventoManutencao,
      UnitOfWorkFactory unitOfWorkFactory)
      : base()
    {
      this.repositorioTipoEventoManutencao = repositorioTipoEventoManutencao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoEventoManutencao request, CancellationToken cancellationToken)
    {
      // The raw request id is wrapped in the domain identity type for the lookup; a null result
      // means no stored type has that identity.
      TipoEventoManutencao categoriaEventoManutencao = await this.repositorioTipoEventoManutencao.Restaurar(new IdentidadeTipoEventoManutencao(request.Identidade), cancellationToken).NoSync();

      if (categoriaEventoManutencao == null)
        return Resultado.Evento(new TipoEventoManutencaoNaoEncontrado(request.Identidade));

      var novoNome = new NomeEntidade(request.NovoNome);

      // AlterarNome mutates the in-memory aggregate and reports what happened as a collection of
      // domain events, which decides the next steps.
      DomainEventCollection eventos = categoriaEventoManutencao.AlterarNome(novoNome);

      // The no-change check runs before the uniqueness query, so when nothing changed the
      // repository is not queried and the caller gets an empty result instead of a duplicate-name
      // event.
      if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
        return Resultado.NenhumEvento;

      // The aggregate is already renamed in memory here; returning leaves it unsaved, so the
      // stored name is untouched.
      if (await this.repositorioTipoEventoManutencao.NomeExiste(novoNome, cancellationToken).NoSync())
        return Resultado.Evento(new NomeTipoEventoManutencaoJaExiste(novoNome.Valor));

      using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
      {
        // Begin must complete before Salvar uses unitOfWork.Context.
        await unitOfWork.Begin().NoSync();

        await this.repositorioTipoEventoManutencao.Salvar(categoriaEventoManutencao, unitOfWork.Context).NoSync();

        // Commit is reached only if Salvar completes; an exception skips it, and the using block
        // still disposes the unit of work.
        unitOfWork.Commit();
      }

      // The success event carries the raw request name string, not novoNome.Valor.
      return Resultado.Evento(new NomeTipoEventoManutencaoAlterado(request.Identidade, request.NovoNome));
    }
  }
}
#pragma warning restore SA1600 // Elementos documentados
