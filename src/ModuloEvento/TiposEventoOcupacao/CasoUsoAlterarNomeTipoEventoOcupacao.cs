/*
 * Renames an occupation event type. It follows the same sequence as the maintenance variant:
 * restore by identity, apply the name to the aggregate, skip when nothing changed, reject a name
 * already in use, then save within a begun-and-committed unit of work. Every result, success or
 * failure, comes back as event messages rather than exceptions.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoOcupacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Eventos;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable SA1600 // Elementos devem ser documentados
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoOcupacao
{
  internal sealed class CasoUsoAlterarNomeTipoEventoOcupacao :
    CommandHandler<AlterarNomeTipoEventoOcupacao>
  {
    private readonly RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoAlterarNomeTipoEventoOcupacao(
      RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao,
      UnitOfWorkFactory unitOfWorkFactory)
      : base()
    {
      this.repositorioTipoEventoOcupacao = repositorioTipoEventoOcupacao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoEventoOcupacao request, CancellationToken cancellationToken)
    {
      // A null aggregate means the identity is unknown, and the handler answers with a not-found
      // event carrying the original request id.
      TipoEventoOcupacao categoriaEventoOcupacao = await this.repositorioTipoEventoOcupacao.Restaurar(new IdentidadeTipoEventoOcupacao(request.Identidade), cancellationToken).NoSync();

      if (categoriaEventoOcupacao == null)
        return Resultado.Evento(new TipoEventoOcupacaoNaoEncontrado(request.Identidade));

      var novoNome = new NomeEntidade(request.NovoNome);

      // The rename is applied and its returned events inspected in one expression; only the
      // no-change marker matters here, and any other returned events are not passed to the caller.
      if (categoriaEventoOcupacao.AlterarNome(novoNome).ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
        return Resultado.NenhumEvento;

      // This uniqueness query only runs for an actual change. Returning here discards the
      // in-memory rename without saving it.
      if (await this.repositorioTipoEventoOcupacao.NomeExiste(novoNome, cancellationToken).NoSync())
        return Resultado.Evento(new NomeTipoEventoOcupacaoJaExiste(novoNome.Valor));

      using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
      {
        // The unit of work is begun before its Context is handed to the repository.
        await unitOfWork.Begin().NoSync();

        await this.repositorioTipoEventoOcupacao.Salvar(categoriaEventoOcupacao, unitOfWork.Context).NoSync();

        // Commit follows a successful Salvar only; if Salvar throws, the exception propagates and
        // disposal still runs.
        unitOfWork.Commit();
      }

      // The event reports the request's values, both the raw id and the raw new name string.
      return Resultado.Evento(new NomeTipoEventoOcupacaoAlterado(request.Identidade, request.NovoNome));
    }
  }
}
#pragma warning restore SA1600 // Elementos documentados
