/*
 * Deregisters an occupation event type. It restores the aggregate by identity, then asks the
 * message bus for a count of references to it. It removes the aggregate in a unit of work only
 * when that count is zero. The outcomes not found, still referenced and removed are each returned
 * as a single event message.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoOcupacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Eventos;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable SA1600 // Elementos devem ser documentados
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoOcupacao
{
  internal sealed class CasoUsoDescadastrarTipoEventoOcupacao :
    CommandHandler<DescadastrarTipoEventoOcupacao>
  {
    /// <summary>
    /// The bus is used only to query reference totals, keeping that count outside this repository.
    /// </summary>
    private readonly Bus bus;
    private readonly RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoDescadastrarTipoEventoOcupacao(
      Bus bus,
      RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao,
      UnitOfWorkFactory unitOfWorkFactory)
      : base()
    {
      this.bus = bus;
      this.repositorioTipoEventoOcupacao = repositorioTipoEventoOcupacao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoEventoOcupacao request, CancellationToken cancellationToken)
    {
      var identidade = new IdentidadeTipoEventoOcupacao(request.Identidade);

      TipoEventoOcupacao tipoEvento = await this.repositorioTipoEventoOcupacao.Restaurar(identidade, cancellationToken).NoSync();

      if (tipoEvento == null)
        return Resultado.Evento(new TipoEventoOcupacaoNaoEncontrado(request.Identidade));

      // The count query runs only after the type is confirmed to exist, so an unknown identity
      // never reaches the bus.
      SomaReferenciasTipoEventoOcupacao referenciasTipoEventoOcupacao = await this.CalcularReferenciasTipoEventoOcupacao(identidade, cancellationToken).NoSync();

      // Only a total of zero allows removal; a total of 1 or more returns the refusal event and
      // nothing is deleted.
      if (referenciasTipoEventoOcupacao.Total > 0)
        return Resultado.Evento(new NaoPermitidoDescadastrarTipoEventoOcupacaoComSubordinados(identidade.Valor));

      using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();

        // Remover receives the restored aggregate, not just its identity, together with the begun
        // unit of work's context.
        await this.repositorioTipoEventoOcupacao.Remover(tipoEvento, unitOfWork.Context).NoSync();

        // Commit runs only if Remover completes; otherwise the exception propagates and the using
        // block disposes the unit of work.
        unitOfWork.Commit();
      }

      return Resultado.Evento(new TipoEventoOcupacaoDescadastrado(request.Identidade));
    }

    /// <summary>
    /// Returns the bus task directly without awaiting it; the caller awaits it and reads Total.
    /// </summary>
    private Task<SomaReferenciasTipoEventoOcupacao> CalcularReferenciasTipoEventoOcupacao(IdentidadeTipoEventoOcupacao identidade, CancellationToken cancellationToken)
      => this.bus.Send(new ObterSomaReferenciasTipoEventoOcupacao(identidade.Valor), cancellationToken);
  }
}
#pragma warning restore SA1600 // Elementos documentados
